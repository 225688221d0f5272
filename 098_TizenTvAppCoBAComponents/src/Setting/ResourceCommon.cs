/*
 * Holds the fields that every setting preview card shares. Newtonsoft serializes these public
 * fields under their own names, so renaming one changes the JSON key that the consumer reads.
 */
using Tizen.Tv.App.CoBA.Components.Hotel;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.Tv.App.CoBA.Components.Setting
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
        public string select_loading_mode = null;
    }
}
