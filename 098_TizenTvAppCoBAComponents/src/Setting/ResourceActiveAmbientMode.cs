/*
 * Builds the JSON preview card for the active ambient entry. A fresh ResourcePreview gets the
 * caller's dim flag, a localized subtitle and one packaged animation file used for both icon
 * states, and Newtonsoft then serializes it.
 */
using Newtonsoft.Json;
using Tizen.Tv.App.CoBA.Components.Hotel;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ResourceActiveAmbientMode
    {
        public static string Data(bool flagDim)
        {
            ResourcePreview previewData = new ResourcePreview();
            previewData.extension.dim = flagDim;

            previewData.subtitle = ResourceHotel.Text(ResourceHotel.TextType.TV_SID_ARK_CCMAR_ACTIVE_AMBIENT);
            previewData.focused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "ark_active_ambient.json");
            previewData.unfocused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "ark_active_ambient.json");

            return JsonConvert.SerializeObject(previewData);
        }
    }
}
