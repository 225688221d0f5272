/*
 * Holds fixed layout values for the system top menu line, assigned after the base LayerDetail
 * constructor so they replace its defaults. group_gap is never assigned here and keeps whatever
 * value the base gives it.
 */
namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// Layer Line Detail for System top menu
    /// Tizen.TV.Service.ViewPlugin.Page.SystemTopMenuLineDetail
    /// </summary>
    public class SystemTopMenuLineDetail : LayerDetail
    {
        /// <summary>
        /// Tizen.TV.Service.ViewPlugin.Page.SystemTopMenuLineDetail
        /// </summary>
        public SystemTopMenuLineDetail() : base()
        {
            this.group_divider = false;
            this.layer_height = 21;
            this.content_height = 9;
            this.title_height = 0;
            this.title_type = "none";
            this.layer_focus_type = "lastposition";
            this.description_type = "off";
            // This layer_type is the same string that the launcher detail uses as its layer_style.
            this.layer_type = "systemcommonlist";
            this.focused_scale = 1.0f;
            this.selected_scale = 1.0f;
            this.layer_style = "systemtopmenu";
            this.list_top_padding = 6;
            this.list_left_padding = 9;
            this.item_gap = 8;
            this.title_gap = 0;
            this.expected_width = 9;
        }
    }
}
