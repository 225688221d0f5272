/*
 * Describes the system launcher line as a fixed set of layout values. They are assigned after the
 * base LayerDetail constructor runs, so they replace any defaults it sets.
 */
namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// Layer Line Detail for System launcher
    /// Tizen.TV.Service.ViewPlugin.Page.SystemLauncherLineDetail
    /// </summary>
    public class SystemLauncherLineDetail : LayerDetail
    {
        /// <summary>
        /// Tizen.TV.Service.ViewPlugin.Page.SystemLauncherLineDetail
        /// </summary>
        public SystemLauncherLineDetail() : base()
        {
            this.group_divider = false;
            this.layer_height = 32;
            this.content_height = 19;
            this.title_height = 0;
            // A title font size is set here even though title_type is none and both title_height
            // and title_gap are 0.
            this.title_font_size = 24;
            this.title_type = "none";
            this.layer_focus_type = "lastposition";
            this.description_type = "off";
            this.layer_type = "systemlauncher";
            // Focused items scale to 1.25, while selected items stay at 1.0.
            this.focused_scale = 1.25f;
            this.selected_scale = 1.0f;
            this.layer_style = "systemcommonlist";
            this.item_gap = 4;
            this.list_top_padding = 6;
            this.list_left_padding = 9;
            this.title_gap = 0;
            this.group_gap = 0;
            this.expected_width = 35;
        }
    }
}
