/*
 * Holds the common fields of a menu item's UI description; Newtonsoft serializes these public
 * fields under their exact names, so renaming one changes the JSON keys.
 */
namespace Tizen.Tv.App.CoBA.Components.VisualController
{
    public class ResourceCommon
    {
        public string title = null;
        public string subtitle = null;
        public string focused_icon = null;
        public string unfocused_icon = null;
        public string focused_bg_icon = null;
        public string unfocused_bg_icon = null;
        public string type = null;
        public bool item_separator = false;
        public bool default_focus = false;
        public int select_loading_time = 0;
    }
}
