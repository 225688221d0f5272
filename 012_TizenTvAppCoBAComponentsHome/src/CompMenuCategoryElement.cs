/*
 * Builds the menu tab's UI JSON into UIJson: a title, a focused icon, the SysMultiLayer type,
 * keep_view, and an extension object with bp_id, arrow and colour resources, the menu colour chip
 * and preloading.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompMenuCategoryElement : Element
    {
        public CompMenuCategoryElement(Entity parent, string json = null)
            : base(parent, json)
        {
        }

        public override void Update()
        {
            JObject json = new JObject
            {
                { "title", ResourceTab.Text(ResourceTab.TextType.CATEGORY_TAB_MENU_NAME) },
                { "focused_icon", ResourceTab.Image(ResourceTab.ImageType.FXD_LIST_MORE)},
                { "type", "SysMultiLayer" },
                { "keep_view", true },
                { "extension", new JObject
                {
                    { "bp_id", "com.quavilor.tv.home.sidebar" },
                    { "arrow_url", ResourceTab.Image(ResourceTab.ImageType.Icon_Handle) },
                    { "color_table", ResourceTab.Image(ResourceTab.ImageType.ColorTable) },
                    { "full_mode", FSSystemProperty.IsEdenProfile},
                    { "menu_colorchip", "CC_Home_Option" },
                    { "preloading", true }
                }}
            };
            UIJson = json.ToString();
        }
    }
}
