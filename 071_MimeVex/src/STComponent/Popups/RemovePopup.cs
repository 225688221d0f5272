/*
 * Confirms the removal of a device, IR device or automation with a two-button popup. On Remove it
 * publishes the item id to the matching SmartThingsViewModel request stream and then closes. The
 * constructor stores the RemovePopupItem and then builds the popup body itself. The base
 * constructor calls CreatePopupComponent before deviceItemView is assigned, so that override is
 * left empty. Focus starts on Cancel.
 */
using MimeVex.Style;
using MimeVex.Utility;
using RendaVan.Event;
using RendaVan.STViewModel;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using SmartThingsAppResources.TextResources;
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Application.Utility;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace MimeVex.STComponent.Popups
{
    internal class RemovePopup : STPopupBase
    {
        PopupBottom removePopup;
        RemovePopupItem deviceItemView;

        public RemovePopup(RemovePopupItem currentItem, View currentFocusedView) : base(currentFocusedView)
        {
            Logger.Start();

            deviceItemView = currentItem;
            CreatePopupBody();
        }

        protected override void CreatePopupComponent()
        {

        }

        private void CreatePopupBody()
        {
            // Each "%s" in the message resource is replaced by ItemName, and a missing resource
            // yields a null message because of ?.; the Remove label is reused as both the title
            // and button 0.
            removePopup = new PopupBottom("P_PopupBasicBottom_01")
            {
                Name = "Remove",
                TitleText = Resources.COM_IDWS_MOIP_SKYPE_REMOVE_KR_WEB,
                MessageText = Resources.DREAM_SAC_PHEADER_REMOVE_PS_Q?.Replace("%s", deviceItemView.ItemName),
                ButtonCount = 2
            };

            removePopup.SetButtonText(0, Resources.COM_IDWS_MOIP_SKYPE_REMOVE_KR_WEB);
            removePopup.SetButtonText(1, Resources.COM_SID_CANCEL_ABBR_6);
            removePopup.ButtonEvent += OnButtonEvent;

            popupLayout.Add(removePopup);
            popupLayout.UpdateLayout();
        }

        private void OnButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            // Unlike the OK handlers of the other popups, this one does not check the sender type,
            // only that the event is a click.
            if (e.EventType == PopupBase.EventTypes.ButtonClicked)
            {
                Logger.Info($"Clicked [{e.ButtonIndex}]");

                // Remove
                if (e.ButtonIndex == 0)
                {
                    Logger.Info("Remove and Deactivate! Close this popup");

                    // IrDeviceItemView and DeviceItemView each have their own stream, and any
                    // other ViewType, which here can only be AutomationItemView, goes to the
                    // automation stream. Deactivate follows the publish without waiting for any
                    // result, so the popup closes whatever the removal outcome.
                    if(deviceItemView.ViewType == ItemViewType.IrDeviceItemView)
                    {
                        SmartThingsViewModel.GetInstance().RemoveIRDeviceRequested.OnNext(new Interaction<string>(deviceItemView.ItemId));
                    }
                    else if(deviceItemView.ViewType == ItemViewType.DeviceItemView)
                    {
                        SmartThingsViewModel.GetInstance().RemoveDeviceRequested.OnNext(new Interaction<string>(deviceItemView.ItemId));
                    }
                    else
                    {
                        SmartThingsViewModel.GetInstance().RemoveAutomationRequested.OnNext(new Interaction<string>(deviceItemView.ItemId));
                    }

                    Deactivate();
                }
                // Cancel
                else if (e.ButtonIndex == 1)
                {
                    Logger.Info("Cancel And Deactive! Close this popup");
                    Deactivate();
                }
            }
        }

        protected override void SetFocus()
        {
            Logger.Start();

            // Index 1 is Cancel, so pressing OK straight away closes the popup instead of removing
            // the item.
            removePopup.FocusedButtonIndex = 1;
        }

        /// <summary>
        /// Plain data carrier: ViewType picks the removal stream, ItemId is the value published,
        /// and ItemName fills the message.
        /// </summary>
        public class RemovePopupItem
        {
            public ItemViewType ViewType { get; set; }
            public string ItemId { get; set; }
            public string ItemName { get; set; }
        }

        public enum ItemViewType
        {
            DeviceItemView,
            IrDeviceItemView,
            AutomationItemView
        }
    }
}
