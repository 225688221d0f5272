/*
 * Builds the JSON preview for the zoom to fill setting: a fixed localized title, the caller's dim
 * flag, and a subtitle plus animation path for Off, Zoom 1 or Zoom 2. Unknown values are logged
 * and still serialized with only the title and the dim flag.
 */
using System;

using Tizen.TV.UIFW.UIConfig;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Newtonsoft.Json;

using Tizen.Tv.App.CoBA.Components.Hotel;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ResourceZoomToFill
    {
        /// <summary>
        /// OffMenu, ZoomOption1 and ZoomOption2 are aliases equal to 0, 1 and 2, so passing
        /// ZoomOption1 selects the Zoom1 case.
        /// </summary>
        public enum UIType
        {
            Off = 0,
            Zoom1,
            Zoom2,

            // The names the hotel and setting components (013, 011) give these.
            OffMenu = Off,
            ZoomOption1 = Zoom1,
            ZoomOption2 = Zoom2,
        }

        public static String GetUIResources(UIType type, bool flagDim)
        {
            ResourcePreview preview = new ResourcePreview
            {
                title = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SMNT_CCDEC_ZOOM_TO_FILL),
            };

            // Set before the switch, so the dim state survives even the default path.
            preview.extension.dim = flagDim;

            switch (type)
            {
                case UIType.Off:
                    preview.subtitle = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_OFF);
                    // Each state uses one animation for both its focused and unfocused icons.
                    preview.focused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "172_zoomtofit_off.json");
                    preview.unfocused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "172_zoomtofit_off.json");
                    break;
                case UIType.Zoom1:
                    preview.subtitle = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SMNT_CCDEC_ZOOM_1);
                    preview.focused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "173_zoomtofit_01.json");
                    preview.unfocused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "173_zoomtofit_01.json");
                    break;
                case UIType.Zoom2:
                    preview.subtitle = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SMNT_CCDEC_ZOOM_2);
                    preview.focused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "174_zoomtofit_02.json");
                    preview.unfocused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "174_zoomtofit_02.json");
                    break;
                // Integers outside 0 to 2 reach here; the result lacks a subtitle and icons but is
                // still returned as JSON.
                default:
                    FSLogger.Debug("Wrong type !!! : " + type.ToString());
                    break;
            }

            return JsonConvert.SerializeObject(preview);
        }
    }
}
