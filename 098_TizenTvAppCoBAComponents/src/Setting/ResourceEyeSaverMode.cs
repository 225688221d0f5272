/*
 * Turns an eye saver level into a serialized preview card. The title is always the eye saver mode
 * text and the dim flag comes from the caller. The switch then picks the subtitle and one
 * animation file per level, and that file is used for both icon states.
 */
using Newtonsoft.Json;
using Tizen.Tv.App.CoBA.Components.Hotel;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ResourceEyeSaverMode
    {
        public enum UIType
        {
            Off,
            Low,
            High,
        }

        public static string GetUIResources(UIType type, bool flagDim)
        {
            ResourcePreview previewData = new ResourcePreview()
            {
                title = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SMNT_CAJUL_EYE_SAVER_MODE),
            };

            // Set after the initializer because extension is created by the ResourcePreview
            // constructor.
            previewData.extension.dim = flagDim;

            // Off takes its subtitle from the setting text table by string ID, while Low and High
            // use hotel text constants.
            switch (type)
            {
                case UIType.Off:
                    previewData.subtitle = ResourceSettingHelper.Text("TV_SID_EDEN_STATUS_OFF");
                    previewData.focused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "99_eyesavermode_Off.json");
                    previewData.unfocused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "99_eyesavermode_Off.json");
                    break;
                case UIType.Low:
                    previewData.subtitle = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_LOW);
                    previewData.focused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "99_eyesavermode_low.json");
                    previewData.unfocused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "99_eyesavermode_low.json");
                    break;
                case UIType.High:
                    previewData.subtitle = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_HIGH);
                    previewData.focused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "99_eyesavermode_high.json");
                    previewData.unfocused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "99_eyesavermode_high.json");
                    break;
                // Only reached by a value cast outside the three members; it logs and leaves
                // subtitle and icons null, so the card still serializes with its title.
                default:
                    FSLogger.Debug($"Wrong type !!! : {type}");
                    break;
            }

            return JsonConvert.SerializeObject(previewData);
        }
    }
}
