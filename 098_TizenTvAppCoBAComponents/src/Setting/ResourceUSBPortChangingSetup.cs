/*
 * Builds the JSON preview for the USB port changing setup menu. Every call starts a
 * ResourcePreview with the same localized title, fills in a subtitle and one animation path for
 * the port type, and serializes the result with Json.NET. Aliased enum names carry the same
 * numbers as the originals, so they pick the same preview. A type without a case is logged and
 * still returns JSON holding only the title.
 */
using System;

using Tizen.TV.UIFW.UIConfig;
using Tizen.Applications;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Components.Hotel;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ResourceUSBPortChangingSetup
    {

        /// <summary>
        /// Values run from Auto at 0 through Device at 8, then BACK at 9; the aliases below add no
        /// new values.
        /// </summary>
        public enum UIType
        {
            Auto = 0,
            UsbC,
            ThunderBolt,
            HubCable,
            HubCable1,
            HubCable2,
            HubCable3,
            HubCable4,
            Device,

            // The names the hotel and setting components (013, 011) give these.
            BACK,
            /// <summary>
            /// USB equals Device (8) and USB_HUB1 equals HubCable1 (5), so a caller passing USB
            /// gets the Device preview. C# forbids two case labels with the same value, which is
            /// why the switch names only the originals.
            /// </summary>
            USB = Device,
            USBC = UsbC,
            USBC_THUNDERBOLT = ThunderBolt,
            USB_SINGLE_HUB = HubCable,
            USB_HUB1 = HubCable1,
        }

        public static String GetUIResources(UIType type)
        {
            // The title is the same for every type, so it is set once before the switch; only the
            // subtitle and icons depend on the type.
            ResourcePreview preview = new ResourcePreview
            {
                title = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SMNT_CCDEC_USB_PORT_CHAING_SETUP),
            };

            switch (type)
            {
                case UIType.Auto:
                    preview.subtitle = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SMNT_CCDEC_CHANGE_AUTOMATICALLY);
                    // The focused and unfocused states point to the same JSON animation, so the
                    // icon does not change on focus.
                    preview.focused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "178_usb_port_charging_auto.json");
                    preview.unfocused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "178_usb_port_charging_auto.json");
                    break;
                case UIType.UsbC:
                    preview.subtitle = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SMNT_CASEP_USB_C);
                    preview.focused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "179_usb_port_charging_usb_c.json");
                    preview.unfocused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "179_usb_port_charging_usb_c.json");
                    break;
                case UIType.ThunderBolt:
                    preview.subtitle = ResourceHotel.Text(ResourceHotel.TextType.TV_SID_SMNT_CDMAR_THUNDERBOLT_USB_C);
                    // ThunderBolt reuses the USB-C animation file; only its subtitle tells the two
                    // apart.
                    preview.focused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "179_usb_port_charging_usb_c.json");
                    preview.unfocused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "179_usb_port_charging_usb_c.json");
                    break;
                case UIType.HubCable:
                    preview.subtitle = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SMNT_CCDEC_USB_HUB_CABLE);
                    preview.focused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "192_usb_port_charging.json");
                    preview.unfocused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "192_usb_port_charging.json");
                    break;
                case UIType.HubCable1:
                    preview.subtitle = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SMNT_CCDEC_USB_HUB_CABLE_1);
                    preview.focused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "180_usb_port_charging_hub_cable_1.json");
                    preview.unfocused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "180_usb_port_charging_hub_cable_1.json");
                    break;
                case UIType.HubCable2:
                    preview.subtitle = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SMNT_CCDEC_USB_HUB_CABLE_2);
                    preview.focused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "181_usb_port_charging_hub_cable_2.json");
                    preview.unfocused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "181_usb_port_charging_hub_cable_2.json");
                    break;
                case UIType.HubCable3:
                    preview.subtitle = ResourceHotel.Text(ResourceHotel.TextType.TV_SID_SMNT_CDMAR_USB_HUB_CABLE_3);
                    preview.focused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "190_usb_port_charging_hub_cable_3.json");
                    preview.unfocused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "190_usb_port_charging_hub_cable_3.json");
                    break;
                case UIType.HubCable4:
                    preview.subtitle = ResourceHotel.Text(ResourceHotel.TextType.TV_SID_SMNT_CDMAR_USB_HUB_CABLE_4);
                    preview.focused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "191_usb_port_charging_hub_cable_4.json");
                    preview.unfocused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "191_usb_port_charging_hub_cable_4.json");
                    break;
                case UIType.Device:
                    // Device uses the smart monitor animation, with a device-name string as its
                    // subtitle.
                    preview.subtitle = ResourceHotel.Text(ResourceHotel.TextType.REP_DEVICE_ODYSSEY_ARK);
                    preview.focused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "182_usb_port_charging_smartmonitor.json");
                    preview.unfocused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "182_usb_port_charging_smartmonitor.json");
                    break;
                // BACK (9) and any integer cast outside the enum reach here; the subtitle and
                // icons stay unset, and the preview is still serialized and returned.
                default:
                    FSLogger.Debug("Wrong type !!! : " + type.ToString());
                    break;
            }

            // Serialization runs on every path, so even an unknown type yields a JSON string
            // carrying the title.
            return JsonConvert.SerializeObject(preview);
        }
    }
}
