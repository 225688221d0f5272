/*
 * Sets the layout values for a partial UI list line. The constructor runs the base LayerDetail
 * constructor first and then overwrites its fields with constants, so these values replace any
 * defaults the base sets.
 */
namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// Layer Detail for partial UI
    /// Tizen.TV.Service.ViewPlugin.Page.PartialUILineDetail01
    /// </summary>
    public class PartialUILineDetail01 : LayerDetail
    {
        /// <summary>
        /// Tizen.TV.Service.ViewPlugin.Page.PartialUILineDetail01
        /// </summary>
        public PartialUILineDetail01() : base()
        {
            // Of the three line details, only this one turns on the group divider and gives a
            // nonzero title height and group gap.
            this.group_divider = true;
            this.layer_height = 43;
            this.content_height = 26;
            this.title_height = 6;
            this.title_type = "group";
            this.layer_colorchip = "CC_BG200";
            this.layer_focus_type = "lastposition";
            this.description_type = "off";
            this.layer_type = "partialuilist";
            this.focused_scale = 1.2f;
            this.selected_scale = 1.1f;
            this.layer_style = "partialuilist01";
            this.list_top_padding = 2;
            this.list_left_padding = 9;
            this.title_gap = 2;
            this.group_gap = 5;
            this.expected_width = 32;
        }
    }
}
