/*
 * Produces the serialized preview card for the Bluetooth device list entry. It fills in dim, a
 * subtitle looked up by string ID, and one quick-setting animation path that is used for both the
 * focused and the unfocused icon.
 */
using Newtonsoft.Json;

using Tizen.Tv.App.CoBA.Components.Hotel;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ResourceBTDeviceList
    {
        public static string Data(bool flagDim)
        {
            ResourcePreview previewData = new ResourcePreview();
            previewData.extension.dim = flagDim;

            previewData.subtitle =
            previewData.subtitle = ResourceSettingHelper.Text("TV_SID_MENU_BLUETOOTH_DEVICE_LIST");
            previewData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/160_bt_connection.json");
            previewData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/160_bt_connection.json");

            return JsonConvert.SerializeObject(previewData);
        }
    }
}
