/*
 * Option popup for an IR device card that offers device control. A click resolves the device,
 * either from the constructor or from the card's view model. For the control option, it launches
 * the partial app with the device serialized as JSON plus the location and room names. A
 * deregister option instead publishes a visibility request carrying the DeviceId and false. Both
 * actions deactivate the popup.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.GarvaVel;
using MimeVex.STComponent.CustomCard;
using MimeVex.STComponent.DynamicList.Card;
using MimeVex.STComponent.ViewModels.Items;
using RendaVan.Common;
using RendaVan.Event;
using RendaVan.STViewModel;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using ObservableValueTuple = System.ValueTuple<string, bool>;
using MimeVex.Settings.Utility;
using SmartThingsAppResources.TextResources;

namespace MimeVex.STComponent.Popups
{
    internal class IRDeviceCardOptionList : OptionListPopup
    {
        private STRoundedCard selectedCard;
        private readonly string roomName;
        private readonly string locationName;
        private readonly IRDevice device;

        public IRDeviceCardOptionList(STRoundedCard card, IRDevice device, View currentFocusedView, string roomName, string locationName) : base(currentFocusedView)
        {
            selectedCard = card;
            this.roomName = roomName;
            this.locationName = locationName;
            this.device = device;
        }

        protected override void CreateOptionListItem()
        {
            // Only the device-control item is created here.
            optionListItems = new List<OptionListItem>()
            {
                new OptionListItem() { Text = Resources.TV_SID_DEVICEGRAPH_CAMAR_DEVICE_CONTROL, ResourceUrl = "st_listoption_ic_quick_option_control.svg" },
            };
        }

        protected async override void OnListOptionItemClickEventAsync(object sender, ListBase.ItemClickEventArgs e)
        {
            Logger.Info($"click index {e.ItemIndex}");

            //Check request lock
            if (!(selectedCard is IDynamicCard card) || !(card.DataContext is CommonDeviceViewModel viewModel))
            {
                Logger.Error("Selected card is not dynamic card or data is null.");
                return;
            }


            // The device given to the constructor takes priority. The card's view model data is
            // used only when that device is null, and only if the data is an IRDevice.
            IRDevice irdevicemodel = device ?? viewModel.Data as IRDevice;
            if (irdevicemodel == null)
            {
                Logger.Error("Device is null.");
                return;
            }

            // Options are told apart by their text, compared against the same resource strings.
            if (optionListItems[e.ItemIndex].Text == Resources.TV_SID_DEVICEGRAPH_CAMAR_DEVICE_CONTROL)
            {
                LaunchSmartThingsPartialApp(irdevicemodel);
                Deactivate();
            }
            else if (optionListItems[e.ItemIndex].Text == Resources.TV_SID_DEREGISTER)
            {
                ObservableValueTuple tuple = new ObservableValueTuple(irdevicemodel.DeviceId, false);

                // The tuple pairs the DeviceId with a false visibility flag and is sent as an
                // Interaction to subscribers of IRDeviceVisibilityRequested.
                SmartThingsViewModel.GetInstance().IRDeviceVisibilityRequested.OnNext(new Interaction<ObservableValueTuple>(tuple));
                Deactivate();
            }

            isOptionItemClicked = true;

        }
        private void LaunchSmartThingsPartialApp(IRDevice device)
        {
            Logger.Start();
            Logger.Info($"IRDeviecItem data : {device}, {locationName}, {roomName}");

            var appControl = new AppControl
            {
                ApplicationId = CommonUtility.PartialAppId,
            };

            // The partial app receives these extra data keys: mode, launch status, the device as
            // JSON, and the location and room names.
            appControl.ExtraData.Add("mode", "ir_control");
            appControl.ExtraData.Add("db_app_status", "AppLaunched");
            appControl.ExtraData.Add("data", JsonConvert.SerializeObject(device));
            // A null or empty location falls back to the device-near OSD text. A null or empty
            // room name falls back to the no-room-assigned name.
            appControl.ExtraData.Add("location", (!string.IsNullOrEmpty(locationName) ? locationName : SettingsUtil.GetDeviceNearOSD()));
            appControl.ExtraData.Add("roomName", (!string.IsNullOrEmpty(roomName) ? roomName : RoomName.NoRoomAssigned));

            CommonUtility.SendAppControlRequest(appControl);
            Logger.Info($"{appControl.ApplicationId} launched.");
        }
    }
}
