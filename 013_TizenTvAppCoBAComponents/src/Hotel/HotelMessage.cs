/*
 * Hooks a hotel handler into Message's discard-message-box events. Register and unregister pass
 * one static delegate, and the handler responds only to NET_DISABLED, by showing its own popup.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.CoBA.Components.Hotel
{
    public sealed class HotelMessage
    {
        /// <summary>
        /// One shared delegate instance, so UnregisterHotelMessage passes the same object that
        /// RegisterHotelMessage added.
        /// </summary>
        private static readonly Message.DiscardMsgBoxHandler handler = HotelDiscardMsgBoxHandler;
        public static void RegisterHotelMessage()
        {
            Message.RegisterEventHandler(handler);
        }

        public static void UnregisterHotelMessage()
        {
            Message.UnregisterEventHandler(handler);
        }

        /// <summary>
        /// Returns true after showing the popup for NET_DISABLED, and false for every other type.
        /// </summary>
        private static bool HotelDiscardMsgBoxHandler(Message.Type msgBoxType)
        {
            FSLogger.Info("msgBoxType:" + msgBoxType.ToString());
            if (msgBoxType == Message.Type.NET_DISABLED)
            {
                return ShowNetworkDisableMessage();
            }

            return false;
        }

        private static bool ShowNetworkDisableMessage()
        {
            // The single OK button is given null as its second argument.
            List<MessageBox.Button> btnList = new List<MessageBox.Button>()
            {
                new MessageBox.Button(ResourceSetting.Text(ResourceSetting.TextType.OK), null)
            };
            MessageBox msg = new MessageBox(ResourceHotel.Text(ResourceHotel.TextType.POPUP_TITLE_NOTI), ResourceHotel.Text(ResourceHotel.TextType.POPUP_CANNOT_OPERATE_LINKED_DEVICE), btnList, 0, DimType.Fullview);
            msg.Show();
            return true;
        }
    }
}
