using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.ViewPlugin.Lifestyle
{
    /// <summary>
    /// SettingUIJson is used to declare the PlateSetting UI Configuration details.
    /// </summary>
    internal class SettingUIJson
    {
        /// <summary>
        /// title property is used to set the title of the UI.
        /// </summary>
        public string title { get; set; }
        /// <summary>
        /// subtitle property is used to set the subtitle of the UI.
        /// </summary>
        public string subtitle { get; set; }
        /// <summary>
        /// subtitle2 property is used to set the subtitle2 of the UI.
        /// </summary>
        public string subtitle2 { get; set; }
        /// <summary>
        /// description property is used to set the description of the UI.
        /// </summary>
        public string description { get; set; }
        /// <summary>
        /// title_icon property is used to set the title icon of the UI.
        /// </summary>
        public string title_icon { get; set; }
        /// <summary>
        /// lf_focused_icon property is used to set the left focused icon of the UI.
        /// </summary>
        public string lf_focused_icon { get; set; }
        /// <summary>
        /// lf_unfocused_icon property is used to set the left unfocused icon of the UI.
        /// </summary>
        public string lf_unfocused_icon { get; set; }
        /// <summary>
        /// focused_bg_icon property is used to set the focused background icon of the UI.
        /// </summary>
        public string focused_bg_icon { get; set; }
        /// <summary>
        /// unfocused_bg_icon property is used to set the unfocused background icon of the UI.
        /// </summary>
        public string unfocused_bg_icon { get; set; }
        /// <summary>
        /// type property is used to set the type of the UI.
        /// </summary>
        public string type { get; set; }
        /// <summary>
        /// item_separator property is used to add an item separator.
        /// </summary>
        public bool item_separator { get; set; }
        /// <summary>
        /// focusable property is used to set the focus.
        /// </summary>
        public bool focusable { get; set; } = true;
        /// <summary>
        /// fixed_position property is used to fixed the position of the UI.
        /// </summary>
        public bool fixed_position { get; set; }
        /// <summary>
        /// default_focus property is used to add the focus to the UI.
        /// </summary>
        public bool default_focus { get; set; }
        /// <summary>
        /// bg_color property is used to set the background color of the UI.
        /// </summary>
        public string bg_color { get; set; }
        /// <summary>
        /// extra_data property is used to declare the extra data.
        /// </summary>
        public JObject extra_data { get; set; }
        /// <summary>
        /// extension property is used to declare the extension details of the UI.
        /// </summary>
        public JObject extension { get; set; }
        /// <summary>
        /// public_extra property is used to declare the public extra data details of the UI.
        /// </summary>
        public JObject public_extra { get; set; }
        /// <summary>
        /// content_detail property is used to declare the content detail details of the UI.
        /// </summary>
        public JObject content_detail { get; set; }

    }
}
