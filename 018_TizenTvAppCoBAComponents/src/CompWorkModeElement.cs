/*
 * Rebuilds this element's UI description as a JSON string in the current menu language. Update
 * first points the shared resource culture at the menu language so that localized strings resolve
 * in it. It then builds a JObject holding a title, a layer type, an icon and a nested extension
 * block of identifiers, resource paths and color-chip names. Finally it stores the serialized text
 * in UIJson.
 */
using System.Globalization;
using Tizen.Tv.App.CoBA.Components.PConScreen;
using Tizen.Tv.App.CoBA.Text.PConScreen;
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Newtonsoft.Json.Linq;

namespace Tizen.Tv.App.CoBA.Components
{
    /// <summary>
    /// element of CompWorkModeElement.
    /// </summary>
    public class CompWorkModeElement : Element
    {
        /// <summary>
        /// Passes the parent and optional JSON straight to the base Element and keeps no state of
        /// its own.
        /// </summary>
        public CompWorkModeElement(Entity parent, string json = null) : base(parent, json)
        {
        }

        /// <summary>
        /// Update Workspace ui json.
        /// </summary>
        public override void Update()
        {
            // Change Language
            string language = Singleton<MenuLanguageUtil>.GetInstance().MenuLanguage();
            CultureInfo cultureInfo = LanguageUtil.ConvertTizenLocaleToCultureInfo(language);
            // This must run before the JObject is built, because the title is read from Resources
            // afterwards; reversing the order would give the title in the previous culture.
            Resources.Culture = cultureInfo;
            FSLogger.Debug($"Resources.Culture : {Resources.Culture}");

            // All values are strings except sync_range, which is stored as the integer 4.
            JObject uiJson = new JObject
            {
                { "title", Resources.COM_SID_WORKSPACE_CBDEC_WORKSPACE},
                { "type", "MultiMediaLayer"},
                { "focused_icon", ResourcePConScreen.GetImageResource("smartmonitor_home_i_mode_workmode.svg") },
                { "extension", new JObject
                    {
                        { "bp_id", "com.quavilor.tv.home.work" },
                        { "root_id", "d/work.category" },
                        { "sync_range", 4 },
                        { "lighting_url", ResourcePConScreen.GetImageResource("home_i_modelighting_workspace.svg") },
                        { "lighting_url_portrait", ResourcePConScreen.GetImageResource("home_i_modelighting_workspace_vertical.svg") },
                        { "selected_icon", ResourcePConScreen.GetImageResource("smartmonitor_home_i_mode_selected_workmode.svg") },
                        { "loading_icon", ResourcePConScreen.GetImageResource("loading_workmode.json") },
                        { "color_table", ResourcePConScreen.GetImageResource("Workspace_custom_colortable_2022.json") },
                        { "sidebar_fold_colorchip", "CC_Workspace_Side_1" },
                        { "sidebar_spread_colorchip", "CC_Workspace_Side_2" },
                        { "sidebar_system_colorpreset", "CP_Workspace_Icon_1" },
                        { "sidebar_system_color_normal", "CC_Workspace_Icon_100" },
                        { "sidebar_system_color_selected", "CC_Workspace_Icon_70" },
                        { "sidebar_system_color_disabled", "CC_Workspace_Icon_30" },
                        { "bg_colorchip","CC_Home_BG_1" },
                        { "bg_bottom_colorchip","CC_Home_BG_2"},
                        { "app_id", ResourcePConScreen.PACKAGE_ID},
                    }
                }
            };

            // Each call replaces the previous UIJson completely with the newly serialized object.
            UIJson = uiJson.ToString();
        }
    }
}
