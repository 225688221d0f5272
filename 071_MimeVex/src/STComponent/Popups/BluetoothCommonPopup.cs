/*
 * Shows a Yes/No bottom popup asking the user to confirm either switching from one Bluetooth
 * device to another or deregistering a device. The constructor stores the confirm type and both
 * devices, then builds the popup at once. Yes closes the popup and calls InitBTHandler with the
 * matching PERFORM_* type. No calls DeInitBTHandler and then closes. Focus starts on No.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using ZenlaLix.Enum;
using RendaVan.STViewModel;
using RendaVan;
using SmartThingsAppResources.TextResources;
using TextResources = SmartThingsAppResources.TextResources;
using Interactor = RendaVan.Event.Interaction<ZenlaLix.Enum.BTConnectionType>;
using ZenlaLix.AppCoreData;
using MimeVex.BluetoothHandler;
using ZenlaLix.Common;

namespace MimeVex.STComponent.Popups
{
    public class BluetoothCommonPopup : STPopupBase
    {
        Tizen.TV.FLUX.Component.PopupBottom btCommonPopup = null;
        /// <summary>
        /// The constructor always overwrites this default with the type passed in.
        /// </summary>
        private readonly BTConnectionType connectionType = BTConnectionType.NUM_OF_CONNECTION_STATES;
        readonly BTDevice device;
        /// <summary>
        /// Read only for NEED_USER_CONFIRM_TO_CONNECT, where its Name fills the message. It must be
        /// non-null in that case.
        /// </summary>
        readonly BTDevice prevDevice;
        public BluetoothCommonPopup(View currentFocusedView, BTConnectionType connectionType, BTDevice device, BTDevice prevDevice) : base(currentFocusedView)
        {
            this.connectionType = connectionType;
            this.device = device;
            this.prevDevice = prevDevice;
            // Called after the fields are set because CreatePopup reads all three. The base hook
            // CreatePopupComponent is left empty.
            this.CreatePopup();
        }

        protected override void CreatePopupComponent()
        {
        }

        private void CreatePopup()
        {
            Logger.Start();
            Logger.Info($"ConnectionType : {connectionType}");

            string title = string.Empty;
            string content = string.Empty;

            // Any type other than NEED_USER_CONFIRM_TO_CONNECT gets the deregister title and text.
            if (connectionType == BTConnectionType.NEED_USER_CONFIRM_TO_CONNECT)
            {
                title += TextResources.Resources.TV_SID_CONNECT;
            
            // The ?. yields null when the resource is missing, and appending null leaves content
            // empty. Otherwise "{0}" becomes the previous device's name and "{1}" the new one's.
            content += TextResources.Resources.TV_SID_MIX_LIKE_DISCONNECT_AND_CONENCT?.Replace("{0}", prevDevice.Name).Replace("{1}", device.Name);
            }
            else  //NEED_USER_CONFIRM_TO_DELETE
            {
                title += TextResources.Resources.TV_SID_DEREGISTER;

                // Only "{0}" is replaced, with the name of the device being deregistered.
                content += TextResources.Resources.TV_SID_DEVICEGRAPH_MIX_CAAUG_DO_WANT_DEREGISTER_A_AGAIN_ADD?.Replace("{0}", device.Name);
            }

            btCommonPopup = new Tizen.TV.FLUX.Component.PopupBottom("P_PopupBasicBottom_01")
            {
                Name = "BTCommonPopup Popup",
                TitleText = title,
                MessageText = content,
                ButtonCount = 2,
            };
            // Index 0 is Yes and index 1 is No. OnButtonEvent and SetFocus depend on these
            // positions.
            btCommonPopup.SetButtonText(0, TextResources.Resources.COM_SID_YES);
            btCommonPopup.SetButtonText(1, TextResources.Resources.COM_SID_NO);
            btCommonPopup.ButtonEvent += OnButtonEvent;
            this.popupLayout.Add(btCommonPopup);
            this.popupLayout.UpdateLayout();

        }

        private void OnButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            Logger.Start();
            // Only click events are acted on; other button event types are ignored.
            if (e.EventType == PopupBase.EventTypes.Click)
            {
                Logger.Info($"Clicked [{e.ButtonIndex}]");
                if (e.ButtonIndex == 0)
                {
                    Logger.Info("Send Yes button clicked event to Bluetooth Handler");
                    this.Deactivate();
                    BluetoothConnectionHandler bluetoothConnectionHandler = BluetoothConnectionHandler.GetInstance();

                    // For any other confirm type, Yes only closes the popup and nothing is sent to
                    // the handler.
                    if (connectionType == BTConnectionType.NEED_USER_CONFIRM_TO_DELETE)
                    {
                        bluetoothConnectionHandler.InitBTHandler(previousFocusedView, device, BTConnectionType.PERFORM_TV_DELETE);
                    }
                    else if (connectionType == BTConnectionType.NEED_USER_CONFIRM_TO_CONNECT)
                    {
                        bluetoothConnectionHandler.InitBTHandler(previousFocusedView, device, BTConnectionType.PERFORM_DEVICE_CHANGE);
                    }
                 }
                else if (e.ButtonIndex == 1)
                {
                    Logger.Info("No button clicked");
                    BluetoothConnectionHandler bluetoothConnectionHandler = BluetoothConnectionHandler.GetInstance();
                    // No releases the handler's state before the popup closes.
                    bluetoothConnectionHandler.DeInitBTHandler();
                    Logger.Info("Deactive! Close this popup");
                    this.Deactivate();
                }
            }
        }

        /// <summary>
        /// With focus on index 1, pressing select right away answers No.
        /// </summary>
        protected override void SetFocus()
        {
            Logger.Info("Setting focus");
            // Focus at NO button
            btCommonPopup.FocusedButtonIndex = 1;
        }
    }
}
