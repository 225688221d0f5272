using Newtonsoft.Json;

namespace Tizen.Tv.App.CoBA.Components.VisualController
{
    public sealed class ResourceFlexMove
    {
        /// <summary>
        /// Builds the preview description for the flex move entry and returns it as JSON; enable
        /// false sets extension.dim true. ResourceHelper.Text throws when the string is missing,
        /// and that exception reaches the caller.
        /// </summary>
        public static string Data(bool enable)
        {
            ResourcePreview rp = new ResourcePreview();
            rp.subtitle = ResourceHelper.Text("TV_SID_ARK_CCMAR_FLEX_MOVE_SCREEN");
            rp.focused_icon = ResourceHelper.GetResourcePath("luxo_quicksetting/05_scale_move.json");
            rp.unfocused_icon = ResourceHelper.GetResourcePath("luxo_quicksetting/05_scale_move.json");
            rp.select_loading_time = 20;
            rp.extension.dim = !enable;

            return JsonConvert.SerializeObject(rp);
        }
    }
}
