/*
 * Describes the launcher entry and its extension settings; ToString turns the whole object into
 * JSON with Newtonsoft.Json. No property carries a null-handling attribute, so unset strings
 * appear as null.
 */
using Newtonsoft.Json;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
   
    public class UIJsonLauncher
    {
        public string title { get; set; }
        public string focused_icon { get; set; }
        public string type { get; set; }
        /// <summary>
        /// Created with the launcher, so callers can set extension fields without a null check.
        /// </summary>
        public UIJsonLauncherExtension extension { get; set; } = new UIJsonLauncherExtension();

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    public class UIJsonLauncherExtension
    {
        public string bp_id { get; set; }
        public string root_id { get; set; }
        public string selected_icon { get; set; }
        public string loading_icon { get; set; }
        public string sidebar_fold_colorchip { get; set; }
        public string sidebar_spread_colorchip { get; set; }
        public string lighting_url { get; set; }
        public string lighting_url_portrait { get; set; }
        public string bg_colorchip { get; set; }
        public string bg_bottom_colorchip { get; set; }
        public string color_table { get; set; }
        public string menu_colorchip { get; set; }
        public string sidebar_system_colorpreset { get; set; }
        public string sidebar_system_color_normal { get; set; }
        public string sidebar_system_color_selected { get; set; }
        public string sidebar_system_color_disabled { get; set; }
        /// <summary>
        /// A plain int, so it is always written and reads 0 when never set, unlike the nullable
        /// sync_range of rows and sections.
        /// </summary>
        public int sync_range { get; set; }
        public string bg_gradient_url { get; set; }
    }
}
