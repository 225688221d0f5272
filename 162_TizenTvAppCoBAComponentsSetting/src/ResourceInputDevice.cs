/*
 * Builds the fixed JSON preview for the input device manager quick setting tile and serializes it
 * with Json.NET. It sets one subtitle and uses the same icon for both focus states. It takes no
 * input and sets no title or dim flag.
 */
using Tizen.Tv.App.CoBA.Components.Hotel;
namespace Tizen.Tv.App.CoBA.Components.Setting
{
    using Newtonsoft.Json;

    /// <summary>
    /// This sealed class defines resource list for InputDevice.
    /// </summary>
    public sealed class ResourceInputDevice
    {
        public static string Data()
        {
            ResourcePreview res = new ResourcePreview();
            res.subtitle = ResourceSettingHelper.Text("COM_TV_SID_MENU_INPUT_DEVICE_MANAGER");
            res.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/159_input_device_manager.json");
            res.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/159_input_device_manager.json");
            return JsonConvert.SerializeObject(res);
        }
    }
}
