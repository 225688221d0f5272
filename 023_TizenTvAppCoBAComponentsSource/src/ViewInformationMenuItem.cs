/*
 * Defines the view-information menu item. On selection it asks its handler for USB detail info,
 * turns that into UI JSON and passes it to the launch_usb_detail_info service when that service
 * reports ready. Its title comes from the source information menu resource.
 */
using Tizen.Tv.App.CoBA.Components.Source;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using static Tizen.Tv.App.CoBA.Components.Source.ResourceSource;
using MenuItem = Tizen.TV.Service.CoBA.BPI.MenuItem;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    /// <summary>
    /// MenuType of ViewInformation
    /// </summary>
    public sealed class ViewInformationMenuItem : SourceMenuItemBase
    {
        public DelegateGetDetailInformation Handler { get; set; }
        public ViewInformationMenuItem(DelegateGetDetailInformation handler) : base()
        {
            this.ID = "ViewInformation";
            VoiceType = MenuItem.VoiceMenuType.LAUNCH_USB_INFO;
            Handler = handler;
            SourceMenuType = SourceMenuCreator.MenuItemType.ViewInformation;
            // Update runs last in the constructor, so Title is set as soon as the item exists.
            Update();
        }

        /// <summary>
        /// base.OnSelected runs first. If the service is not ready, the JSON is still built, but
        /// only an error is logged.
        /// </summary>
        public override void OnSelected()
        {
            base.OnSelected();
            string uiJson = UpdateViewInformation();

            Dictionary<string, string> payload = new Dictionary<string, string>();
            payload.Add("uiJson", uiJson);
            if (Singleton<ServiceManager>.GetInstance().IsServiceReady("launch_usb_detail_info"))
            {
                Singleton<ServiceManager>.GetInstance().InvokeService("launch_usb_detail_info", payload);
            }
            else
            {
                FSLogger.ErrorC("launch_usb_detail_info service is not ready");
            }
        }

        /// <summary>
        /// Handler must be non-null because it is invoked directly. Its out value is converted to
        /// JSON by UsbDetailInfoResource and logged before being returned.
        /// </summary>
        public string UpdateViewInformation()
        {
            UsbDetailInfo usbDetailInfo;
            Handler.Invoke(out usbDetailInfo);

            string jsonUsbDetailInfo = UsbDetailInfoResource(usbDetailInfo);
            FSLogger.InfoC("USB Detail Info : %s1", jsonUsbDetailInfo);

            return jsonUsbDetailInfo;
        }

        public override void Update()
        {
            Title = MenuTitle(ResourceSource.MenuItem.SOURCE_INFORMATION);
        }
    }
}
