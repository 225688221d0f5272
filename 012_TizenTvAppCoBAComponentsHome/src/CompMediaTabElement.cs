/*
 * Builds the media tab's UI description as JSON and stores the string in UIJson. Top-level keys
 * give the title, the focused icon and the layer type, and a nested "extension" object carries
 * bp_id, icon, lighting and colour-chip settings. One key depends on the disclaimer state, which
 * is why CompMediaTab rebuilds the elements when the disclaimer changes.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompMediaTabElement : Element
    {
        public CompMediaTabElement(Entity parent, string json = null)
            : base(parent, json)
        {
        }

        public override void Update()
        {
            JObject json = new JObject
            {
                { "title", ResourceTab.Text(ResourceTab.TextType.CATEGORY_TAB_MEDIA_NAME) },
                { "focused_icon", ResourceTab.Image(ResourceTab.ImageType.CalFocusedIcon)},
                { "type", "MultiMediaLayer" },
                { "extension", new JObject
                {
                    { "bp_id", "com.quavilor.tv.home.media" },
                    { "selected_icon", ResourceTab.Image(ResourceTab.ImageType.CalSelectedIcon) },
                    { "color_table", ResourceTab.Image(ResourceTab.ImageType.ColorTable) },
                    { "sidebar_fold_colorchip", "CC_Home_side_1" },
                    { "sidebar_spread_colorchip", "CC_Home_side_2" },
                    { "lighting_url_portrait", ResourceTab.Image(ResourceTab.ImageType.LightingUrlPortrait) },
                    { "lighting_url", ResourceTab.Image(ResourceTab.ImageType.LightingUrlDefault) },
                    { "bg_colorchip", "CC_Home_BG_1" },
                    { "bg_bottom_colorchip", "CC_Home_BG_2"},
                    { "menu_colorchip", "CC_Home_Option" },
                    { "sidebar_system_colorpreset", "CP_Home_Icon_1" },
                    { "sidebar_system_color_normal", "CC_Home_Icon_1100" },
                    { "sidebar_system_color_selected", "CC_Home_Icon_2100" },
                    { "sidebar_system_color_disabled", "CC_Home_Icon_130" },
                    { "loading_icon", ResourceTab.Image(ResourceTab.ImageType.GNB_LOADING_ICON) },
                    { "preloading", true },
                }}
            };

            // The cast succeeds because "extension" was created as a JObject above. Adding to it
            // changes the nested object in place, so the ToString call below includes
            // bg_bottom_resource.
            if (!Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault())
            {
                JObject json2 = (JObject)json["extension"];
                json2.Add("bg_bottom_resource", ResourceTab.Image(ResourceTab.ImageType.Ending));
            }
            UIJson = json.ToString();
        }
    }
}
