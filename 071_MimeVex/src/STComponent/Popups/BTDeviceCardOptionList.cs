/*
 * Builds the option menu for a Bluetooth device card and passes the picked action to the
 * BluetoothConnectionHandler singleton. A bonded device gets Connect or Disconnect, depending on
 * whether it is connected, plus Deregister. A click closes the menu first. It then takes the
 * device from the card's view model rather than from the constructor argument, and finds the
 * action by comparing the clicked item's text with the resource strings.
 */
using MimeVex.STComponent.CustomCard;
using Tizen.NUI;
using MimeVex.STComponent.ViewModels.Items;
using MimeVex.BluetoothHandler;
using MimeVex.STComponent.DynamicList.Card;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using SmartThingsAppResources.TextResources;
using TextResources = SmartThingsAppResources.TextResources;
using Tizen.Applications;

namespace MimeVex.STComponent.Popups
{
    class BTDeviceCardOptionList : OptionListPopup
    {
        /// <summary>
        /// Read only in the click handler, where its DataContext supplies the device that is acted
        /// on.
        /// </summary>
        private STRoundedCard selectedCard = null;
        /// <summary>
        /// Used only to decide which items CreateOptionListItem builds.
        /// </summary>
        private BTDevice DeviceData = null;
        #region constructor
        public BTDeviceCardOptionList(BTDevice common, STRoundedCard card, Tizen.NUI.BaseComponents.View currentFocusedView) : base(currentFocusedView)
        {
            selectedCard = card;
            DeviceData = common;
        }
        #endregion constructor
        protected override void CreateOptionListItem()
        {
            Logger.Info($"DeviceData {DeviceData}");
            Logger.Info($"IsBonded {DeviceData.IsBonded}, IsConnected {DeviceData.IsConnected}");
            // Bonded but not connected: Connect plus Deregister. The click handler matches items
            // by Text, so these texts must stay equal to the resource strings compared there.
            if(DeviceData.IsBonded && !DeviceData.IsConnected)
            {
                this.optionListItems = new System.Collections.Generic.List<OptionListItem>()
                {
                    new OptionListItem(){ Text = TextResources.Resources.TV_SID_CONNECT, ResourceUrl = "st_listoption_ic_quick_option_edit.svg"},
                    new OptionListItem(){ Text = TextResources.Resources.TV_SID_DEREGISTER, ResourceUrl ="st_listoption_ic_quick_option_move.svg"},
                };
            }
            else if(DeviceData.IsBonded && DeviceData.IsConnected)
            {
                this.optionListItems = new System.Collections.Generic.List<OptionListItem>()
                {
                    new OptionListItem(){ Text = TextResources.Resources.COM_SID_ACCESSIBILITY_CAFEB_DISCONNECT, ResourceUrl = "st_listoption_ic_quick_option_edit.svg"},
                    new OptionListItem(){ Text = TextResources.Resources.TV_SID_DEREGISTER, ResourceUrl ="st_listoption_ic_quick_option_move.svg"},
                };
            }
            else
            {
                // Unbonded devices fall through here, and this method assigns no optionListItems.
                Logger.Info($"SomeThing is Wrong");
            }
        }

        protected async override void OnListOptionItemClickEventAsync(object sender, Tizen.TV.FLUX.Component.ListBase.ItemClickEventArgs e)
        {
            Logger.Info($"click index {e.ItemIndex}");
            // Deactivating first means the menu closes even when the card lookup below fails and
            // returns.
            this.Deactivate();
            IDynamicCard dynamicCard = selectedCard as IDynamicCard;
            CommonDeviceViewModel vm;
            BTDevice d;
            // Each as-cast in the chain runs only if the previous one succeeded. A non-dynamic
            // card, a DataContext that is not a CommonDeviceViewModel, or Data that is not a
            // BTDevice all lead to the error branch.
            if (dynamicCard != null && (vm = dynamicCard.DataContext as CommonDeviceViewModel) != null && (d = vm.Data as BTDevice) != null)
            {
            }
            else
            {
                Logger.Error("Selected card is not dynamic card or data is null.");
                return;
            }
            if(d != null)
            {
                BluetoothConnectionHandler mBTViewModel = BluetoothConnectionHandler.GetInstance();
                // The action is found by item text, not by position. An index whose text matches
                // none of the three strings dispatches nothing but still sets isOptionItemClicked.
                if (optionListItems[e.ItemIndex].Text == TextResources.Resources.TV_SID_CONNECT)
                {
                    mBTViewModel.InitBTHandler(previousFocusedView, d, BTConnectionType.BT_ON_CONNECTING);
                }
                else if (optionListItems[e.ItemIndex].Text == TextResources.Resources.COM_SID_ACCESSIBILITY_CAFEB_DISCONNECT)
                {
                    mBTViewModel.InitBTHandler(previousFocusedView, d, BTConnectionType.BT_ON_DISCONNECTING);
                }
                else if (optionListItems[e.ItemIndex].Text == TextResources.Resources.TV_SID_DEREGISTER)
                {
                     // Deregister asks for confirmation first. BluetoothCommonPopup turns this
                     // same type into PERFORM_TV_DELETE when the user answers Yes.
                     mBTViewModel.InitBTHandler(previousFocusedView, d, BTConnectionType.NEED_USER_CONFIRM_TO_DELETE);
                }
                isOptionItemClicked = true;
            }
            else
            {
                Logger.Error("Device is null.");
            }
        }
    }
}
