/*
 * Supplies localized strings and the JSON preview for the multi view quick setting tile. Text maps
 * each text type to a fixed string key. Data builds a ResourcePreview that also carries select
 * loading settings, then serializes it with Json.NET. Neither method keeps state.
 */
using Tizen.Tv.App.CoBA.Components.Hotel;
namespace Tizen.Tv.App.CoBA.Components.Setting
{
    using Newtonsoft.Json;

    /// <summary>
    /// This sealed class defines resource list for MV.
    /// </summary>
    public sealed class ResourceMV
    {
        /// <summary>
        /// CANCEL, CONTINUE, MESSAGE and MESSAGE_BOX_TITLE have the same values as the members they
        /// are assigned, so Text returns the same string for an alias and its target. For example,
        /// MESSAGE gives the minimap zoom text.
        /// </summary>
        public enum TextType
        {
            Information,
            MinimapZoomMultiView,
            Continue,
            Cancel,

            // The names the hotel and setting components (013, 011) give these.
            CANCEL = Cancel,
            CONTINUE = Continue,
            MESSAGE = MinimapZoomMultiView,
            MESSAGE_BOX_TITLE = Information,
        }

        public static string Text(TextType type)
        {
            switch (type)
            {
                case TextType.Information:
                    return ResourceSettingHelper.Text("COM_SID_INFORMATION_FEMALEID");
                case TextType.MinimapZoomMultiView:
                    return ResourceSettingHelper.Text("TV_SID_GAMEBAR_CBJUL_MINIMAP_ZOOM_MODE_MULTI_VIEW");
                case TextType.Continue:
                    return ResourceSettingHelper.Text("TV_SID_CONTINUE_YES");
                case TextType.Cancel:
                    return ResourceSettingHelper.Text("COM_SID_CANCEL");
                // This branch is reached only when an integer outside 0 to 3 is cast to TextType.
                // Unlike the game mode Text, it returns an empty string without logging.
                default:
                    return "";
            }
        }

        public static string Data()
        {
            ResourcePreview res = new ResourcePreview();
            // The more tile sets only the loading time, but this tile also sets
            // select_loading_mode.
            res.select_loading_time = 20;
            res.select_loading_mode = "invisible";
            res.subtitle = ResourceSettingHelper.Text("TV_SID_MULTI_VIEW_NAME_KR_REMOTE");
            res.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/161_multiview.json");
            res.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/161_multiview.json");
            return JsonConvert.SerializeObject(res);
        }
    }
}
