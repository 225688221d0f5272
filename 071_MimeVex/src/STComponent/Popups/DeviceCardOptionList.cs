/*
 * Builds and handles the option menu for one device card. The constructor stores the card data and
 * ties the popup to the focused view, so the popup closes itself when that view leaves the window.
 * The CreateOptionListItem override fills the inherited optionListItems from the card's device
 * type, camera count, plugin availability and favorite state. Each click is dispatched by
 * comparing the clicked item's Text with resource strings, with IR devices handled first by
 * HandleIRDeviceClick. Most actions either open a follow-up popup that takes over
 * previousFocusedView, call the favorites view model, or launch another app, and then close this
 * popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Tizen.Applications;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using static Tizen.TV.FLUX.Component.ListBase;

using ZenlaLix.Common;

namespace MimeVex.STComponent.Popups
{
    internal class DeviceCardOptionList : OptionListPopup
    {
        /// <summary>
        /// Card data passed to the constructor; every menu and click decision reads from it.
        /// </summary>
        private DeviceCardOptionListItem selectedDevice;
        /// <summary>
        /// Rebuilt on every CreateDeviceCardOptionListItems call and then copied into
        /// optionListItems.
        /// </summary>
        private List<OptionListItem> deviceCardOptionListItems;

        /// <summary>
        /// Carries what the card knows about its device. IsFavorite chooses between the add and
        /// remove favorite entries, and IsChangeOrder only matters when IsFavorite is true.
        /// </summary>
        public class DeviceCardOptionListItem
        {
            public ZenlaLix.Common.ICommonDevice Device { get; set; }
            public bool IsFavorite { get; set; }
            public bool IsChangeOrder { get; set; }
            public ZenlaLix.Enum.OptionListViewType ViewType { get; set; }
            public MimeVex.STComponent.ViewModels.FavoriteTabViewModel FavoriteTabViewModel { get; set; }
            public MimeVex.STComponent.ViewModels.Items.IFavoriteViewModel FavoriteItemViewModel { get; set; }
        }

        public DeviceCardOptionList(DeviceCardOptionListItem item, View currentFocusedView) : base(currentFocusedView)
        {
            selectedDevice = item;
            viewType = item.ViewType;

            // Subscribes so the popup closes when the card's view is removed from the window.
            // CloseOptionList detaches this handler through previousFocusedView.
            currentFocusedView.RemovedFromWindow += OnParentDeactivated;

            ZenlaLix.Common.Logger.Info($"Device : {item.Device}");
        }

        private void OnParentDeactivated(object sender, EventArgs args)
        {
            ZenlaLix.Common.Logger.Info($"{previousFocusedView?.Name} is removed.");
            CloseOptionList();
        }

        private void CloseOptionList()
        {
            // Follow-up popups set previousFocusedView to null after taking it, and then the
            // detach is skipped.
            if (previousFocusedView != null)
            {
                previousFocusedView.RemovedFromWindow -= OnParentDeactivated;
            }
            Deactivate();
        }

        protected override void CreateOptionListItem()
        {
            // Starts from a new list, so calling this again replaces the menu instead of appending
            // to it.
            optionListItems = new List<OptionListPopup.OptionListItem>();
            CreateDeviceCardOptionListItems();
            deviceCardOptionListItems.ForEach((item) =>
            {
                optionListItems.Add(item);
            });
        }

        /// <summary>
        /// Items are added in a fixed order: control, home CCTV, change order, then one favorite
        /// entry. Exactly one favorite entry (add or remove) is always present.
        /// </summary>
        private void CreateDeviceCardOptionListItems()
        {
            deviceCardOptionListItems = new List<OptionListPopup.OptionListItem>();
            ZenlaLix.Common.Logger.Info($"Selected Device : {selectedDevice.Device}");

            // The install lookup runs only when the device has a non-empty ServerDpUri, because &&
            // short-circuits.
            if (HasServerDpUri() && RendaVan.Common.CommonUtility.IsAppInstalled(RendaVan.Common.CommonUtility.PluginAppId))
            {
                deviceCardOptionListItems.Add(new OptionListPopup.OptionListItem { Text = SmartThingsAppResources.TextResources.Resources.TV_SID_CMS_CONTROL_KR_ST, ResourceUrl = "st_listoption_ic_quick_option_control.svg" });
            }

            // The camera count queries the view model and runs only for a concrete Device that
            // passes IsCameraType. The entry needs at least two online cameras: with three cameras
            // of which two are online, the count is 2 and the entry appears.
            if ((selectedDevice.Device is ZenlaLix.AppCoreData.Device device) && IsCameraType(device) && ActiveCameraCount(device) > 1)
            {
                deviceCardOptionListItems.Add(new OptionListPopup.OptionListItem { Text = SmartThingsAppResources.TextResources.Resources.TV_SID_SMARTTHINGS_HOME_CCTV, ResourceUrl = "st_devicetab_filter_cctv.svg" });
            }

            if (IsFavorite())
            {
                if (selectedDevice.IsChangeOrder)
                {
                    deviceCardOptionListItems.Add(new OptionListPopup.OptionListItem { Text = SmartThingsAppResources.TextResources.Resources.COM_TV_SID_CHANGE_ORDER_KR_CAAUG, ResourceUrl = "st_listoption_ic_quick_option_order.svg" });
                }
                deviceCardOptionListItems.Add(new OptionListPopup.OptionListItem { Text = SmartThingsAppResources.TextResources.Resources.DREAM_SAC_OPT_REMOVE_FROM_FAVORITES, ResourceUrl = "st_listoption_ic_quick_option_removefavorite.svg" });
            }
            else
            {
                deviceCardOptionListItems.Add(new OptionListPopup.OptionListItem { Text = SmartThingsAppResources.TextResources.Resources.DREAM_SAC_OPT_SET_AS_FAVORITE_ABB, ResourceUrl = "st_listoption_ic_quick_option_setfavorite.svg" });
            }
        }

        private bool IsCameraType(ZenlaLix.AppCoreData.Device device)
        {
            if (device.DeviceType == ZenlaLix.Enum.Things.DeviceType.Camera)
            {
                return true;
            }

            // Exact, case-sensitive matches on the sub type let doorbells count as cameras here
            // even when their DeviceType is not Camera.
            if (device.SubDeviceType.Equals("x.com.st.d.doorbell") || device.SubDeviceType.Equals("oic.d.camera") || device.SubDeviceType.Equals("oic.d.doorbell"))
            {
                return true;
            }

            return false;
        }

        private int ActiveCameraCount(ZenlaLix.AppCoreData.Device device)
        {
            // The rooms map is keyed by location. The location is found by asking which room
            // collection contains a Room built from the device's RoomId.
            var rooms = RendaVan.STViewModel.SmartThingsViewModel.GetInstance().GetCurrentRooms();
            var selectedRoom = new ZenlaLix.AppCoreData.Room(device.RoomId);
            // First() throws InvalidOperationException when no location contains that room.
            var selectedLocation = rooms.Where((kv) => kv.Value.Contains(selectedRoom)).Select((kv) => kv.Key).First();

            // Counts only DeviceType.Camera devices that are Online in the same location. Doorbell
            // sub types accepted by IsCameraType are not counted, so a doorbell alone gives 0.
            int activeCameraCount = RendaVan.STViewModel.SmartThingsViewModel.GetInstance().GetAllDevices()
                    .Where((kv) => kv.Key.LocationId == selectedLocation.LocationId)
                    // flatten rooms
                    .SelectMany((kv) => kv.Value)
                    // flatten devices
                    .SelectMany((kv) => kv.Value)
                    // pick cameras
                    .Where((ZenlaLix.AppCoreData.Device c) => c.DeviceType == ZenlaLix.Enum.Things.DeviceType.Camera && c.CloudDeviceStatus == ZenlaLix.Enum.Things.CloudDeviceStatus.Online)
                    // count
                    .Count();

            ZenlaLix.Common.Logger.Info($"camera on {selectedLocation.LocationId}: {activeCameraCount}");
            return activeCameraCount;
        }

        private bool IsFavorite()
        {
            ZenlaLix.Common.Logger.Info($"IsFavorite {selectedDevice.IsFavorite}");
            return selectedDevice.IsFavorite;
        }

        private bool HasServerDpUri()
        {
            if (selectedDevice.Device is ZenlaLix.AppCoreData.Device device)
            {
                ZenlaLix.Common.Logger.Info($"Device : {device.Name}({device.DeviceId}), ServerDpUri : {device.ServerDpUri}");
                // An empty or null URI hides the control entry.
                return !device.ServerDpUri.IsNullOrEmpty();
            }
            return false;
        }

        private bool IsSupportedPluginDeviceType()
        {
            if (selectedDevice.Device is ZenlaLix.AppCoreData.Device device)
            {
                ZenlaLix.Common.Logger.Info($"device.SubDeviceType {device.SubDeviceType}");

                if (device.SubDeviceType.Equals("oic.d.airconditioner") || device.SubDeviceType.Equals("oic.d.airpurifier"))
                {
                    return true;
                }

                if (device.SubDeviceType.Equals("oic.d.robotcleaner"))
                {
                    return true;
                }

                return false;
            }
            return false;
        }

        private bool IsCloudStatus()
        {
            if (selectedDevice.Device is ZenlaLix.AppCoreData.Device device)
            {
                ZenlaLix.Common.Logger.Info($"CloudStatus -> {device.CloudDeviceStatus}");
                return device.CloudDeviceStatus == ZenlaLix.Enum.Things.CloudDeviceStatus.Online;
            }
            return false;
        }

        private void ShowErrorPopup()
        {
            // The error popup receives the focused view, and the field is cleared so this popup no
            // longer refers to it when it closes.
            ErrorPopup popup = new ErrorPopup(previousFocusedView, ErrorPopupType.InternalServerError, "-1", string.Empty);
            previousFocusedView = null;
            popup.Activate();
        }

        /// <summary>
        /// Clicks are matched by item Text, not by index. Two items with the same text would both
        /// resolve to the first branch that matches. The closing steps at the end run only after
        /// any awaited favorite call has finished.
        /// </summary>
        protected override async void OnListOptionItemClickEventAsync(object sender, ItemClickEventArgs e)
        {
            ZenlaLix.Common.Logger.Info($"click index {e.ItemIndex}");

            // IR devices are consumed here whatever item was clicked, so the code below only sees
            // concrete Device cards.
            if (HandleIRDeviceClick(e))
            {
                ZenlaLix.Common.Logger.Info("IR card click");
                return;
            }

            if (!(selectedDevice.Device is ZenlaLix.AppCoreData.Device device))
            {
                ZenlaLix.Common.Logger.Error("Selected card is not dynamic card or data is null.");
                return;
            }

            if (device == null)
            {
                ZenlaLix.Common.Logger.Error("Device is null.");
                return;
            }


            // The clicked index is read from optionListItems, the list built by
            // CreateOptionListItem.
            if (optionListItems[e.ItemIndex].Text == SmartThingsAppResources.TextResources.Resources.SID_EDIT)
            {
                D2SEditPopup popup = new D2SEditPopup(device, previousFocusedView);
                previousFocusedView = null;
                popup.Activate();
            }
            else if (optionListItems[e.ItemIndex].Text == SmartThingsAppResources.TextResources.Resources.DREAM_SAC_OPT_REMOVE_FROM_FAVORITES)
            {
                // A failed removal always shows the error popup. The duplicate error code only
                // adds a log line.
                var (result, errorCode) = await vm.RemoveFavoriteItemByMemberIdAsync(device.DeviceId);
                ZenlaLix.Common.Logger.Info($"Remove favorite result : {result} | errorCode : {errorCode}");
                if (!result)
                {
                    ShowErrorPopup();
                    if (errorCode == ZenlaLix.Enum.ErrorCode.ERROR_FA_DUPLVALUE)
                    {
                        ZenlaLix.Common.Logger.Error($"already requested for memberId: {device.DeviceId}. do nothing");
                    }
                }
            }
            else if (optionListItems[e.ItemIndex].Text == SmartThingsAppResources.TextResources.Resources.DREAM_SAC_OPT_SET_AS_FAVORITE_ABB)
            {
                // The local favorite check avoids a server request when the device is already a
                // favorite.
                if (vm.IsFavoriteItem(device.DeviceId))
                {
                    ToastPopup.Instance.Show(SmartThingsAppResources.TextResources.Resources.DREAM_SAC_BODY_ALREADY_ADDED_TO_FAVORITES);
                }
                else
                {
                    var (result, errorCode) = await vm.AddFavoriteItemAsync(ZenlaLix.Enum.FavoriteType.Device, device.DeviceId, null);
                    ZenlaLix.Common.Logger.Info($"Add favorite result : {result} | errorCode : {errorCode}");
                    if (result)
                    {
                        ToastPopup.Instance.Show(SmartThingsAppResources.TextResources.Resources.DREAM_SAC_BODY_ADDED_TO_FAVORITES);
                    }
                    else
                    {
                        // Three failure outcomes: a request already in progress is only logged, a
                        // duplicate is reported like a success that already happened, and any
                        // other code shows the error popup.
                        if (errorCode == ZenlaLix.Enum.ErrorCode.ERROR_FA_REQUEST_ALREADY)
                        {
                            ZenlaLix.Common.Logger.Error($"already requested for memberId: {device.DeviceId}. do nothing");
                        }
                        else if (errorCode == ZenlaLix.Enum.ErrorCode.ERROR_FA_DUPLVALUE)
                        {
                            ZenlaLix.Common.Logger.Error($"already added favorite : {device.DeviceId}");
                            ToastPopup.Instance.Show(SmartThingsAppResources.TextResources.Resources.DREAM_SAC_BODY_ALREADY_ADDED_TO_FAVORITES);
                        }
                        else
                        {
                            ShowErrorPopup();
                        }
                    }
                }
            }
            else if (optionListItems[e.ItemIndex].Text == SmartThingsAppResources.TextResources.Resources.COM_IDWS_MOIP_SKYPE_REMOVE_KR_WEB)
            {
                RemovePopup popup = new RemovePopup(new RemovePopup.RemovePopupItem
                {
                    ItemId = device.DeviceId,
                    ItemName = device.Name,
                    ViewType = RemovePopup.ItemViewType.DeviceItemView,
                }, previousFocusedView);
                previousFocusedView = null;
                popup.Activate();
            }
            else if (optionListItems[e.ItemIndex].Text == SmartThingsAppResources.TextResources.Resources.COM_TV_SID_CHANGE_ORDER_KR_CAAUG)
            {
                ZenlaLix.Common.Logger.Info("Click Change Order Mode");
                // Change order mode starts only when the card has an item view model. It is keyed
                // by that model's MemberId, not by the DeviceId.
                if (selectedDevice.FavoriteItemViewModel is var favoriteItemViewModel &&
                    favoriteItemViewModel != null)
                {
                    ZenlaLix.Common.Logger.Info("Set Change Order Mode");
                    selectedDevice.FavoriteTabViewModel?.SetChangeOrderMode(favoriteItemViewModel.MemberId);
                }
            }
            else if (optionListItems[e.ItemIndex].Text == SmartThingsAppResources.TextResources.Resources.TV_SID_SMARTTHINGS_HOME_CCTV)
            {
                ZenlaLix.Common.Logger.Info("HomeCCTV Card Clicked => try launch homeCCTV App");

                // Launches the home CCTV app through an app control request with a fixed
                // application id and no extra data.
                RendaVan.Common.CommonUtility.SendAppControlRequest(new AppControl()
                {
                    ApplicationId = "com.quavilor.tv.iot-service-home-cctv_FLUX"
                });
            }
            else if (optionListItems[e.ItemIndex].Text == SmartThingsAppResources.TextResources.Resources.TV_SID_CMS_CONTROL_KR_ST)
            {
                // The ServerDpUri is only logged. The plugin is launched with just the cmd_type
                // parameter.
                ZenlaLix.Common.Logger.Info("Launch Plugin. url : " + device.ServerDpUri);

                var parameters = new Dictionary<string, string> { { "cmd_type", "launch_device_plugin" } };

                RendaVan.Common.CommonUtility.LaunchPluginApp(parameters);
            }

            // Reached by every branch of the text comparison, including clicks that matched none
            // of them.
            CloseOptionList();
            isOptionItemClicked = true;
        }

        /// <summary>
        /// Returns false only when the card is not an IR device, which lets the caller continue.
        /// For IR cards it returns true for any clicked item, but closes the popup only for edit
        /// and remove.
        /// </summary>
        private bool HandleIRDeviceClick(ItemClickEventArgs e)
        {
            if (!(selectedDevice.Device is ZenlaLix.AppCoreData.IRDevice device))
            {
                ZenlaLix.Common.Logger.Error("Selected card is not dynamic card or data is null.");
                return false;
            }

            if (device == null)
            {
                ZenlaLix.Common.Logger.Error("Device is null.");
                return false;
            }

            if (optionListItems[e.ItemIndex].Text == SmartThingsAppResources.TextResources.Resources.SID_EDIT)
            {
                CloseOptionList();
            }
            else if (optionListItems[e.ItemIndex].Text == SmartThingsAppResources.TextResources.Resources.COM_IDWS_MOIP_SKYPE_REMOVE_KR_WEB)
            {
                // The remove popup takes over previousFocusedView before CloseOptionList runs, so
                // closing skips detaching the removal handler.
                RemovePopup popup = new RemovePopup(new RemovePopup.RemovePopupItem
                {
                    ItemId = device.DeviceId,
                    ItemName = device.Name,
                    ViewType = RemovePopup.ItemViewType.IrDeviceItemView,
                }, previousFocusedView);
                previousFocusedView = null;
                popup.Activate();

                CloseOptionList();
            }

            // Set for every IR click, even when no branch matched and the popup stays open.
            isOptionItemClicked = true;
            return true;
        }
    }
}
