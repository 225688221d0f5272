/*
 * Builds the fixed JSON preview for the all settings quick setting tile and serializes it with
 * Json.NET. It sets one subtitle and uses the same icon for both focus states.
 */
using Tizen.Tv.App.CoBA.Components.Hotel;
namespace Tizen.Tv.App.CoBA.Components.Setting
{
    using Newtonsoft.Json;

    /// <summary>
    /// This sealed class defines resource list for MORE.
    /// </summary>
    public sealed class ResourceMore
    {
        public static string Data()
        {
            ResourcePreview res = new ResourcePreview();
            // The loading time is 20, the same as the multi view tile, but select_loading_mode is
            // left unset.
            res.select_loading_time = 20;
            res.subtitle = ResourceSettingHelper.Text("TV_SID_QUICK_ALL_SETTINGS");
            res.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/144_all_settings.json");
            res.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/144_all_settings.json");
            return JsonConvert.SerializeObject(res);
        }
    }
}
