/*
 * Describes a workspace-mode tab as JSON and hands it to the inherited element as text. Update
 * builds a fixed object (localized title, layer type, resource paths, extension settings) and
 * serializes it into UIJson.
 */
using CoBABPI = Tizen.TV.Service.CoBA.BPI;
using CoBACore = Tizen.TV.Service.CoBA.Core;
using CoBACommon = Tizen.TV.Service.CoBA.Common;
using Newtonsoft.Json.Linq;
using TVApp = Tizen.TV.Application;
using Tizen.Tv.App.CoBA.Components.PConScreen;

namespace Tizen.Tv.App.CoBA.Components
{
    public class CompWorkModeTabElement : CoBABPI.Element
    {
        /// <summary>
        /// Passes parent and the optional JSON straight to the base element; this class keeps no
        /// state of its own.
        /// </summary>
        public CompWorkModeTabElement(CoBABPI.Entity parent, string json = null) : base(parent, json)
        {
        }

        /// <summary>
        /// Rebuilds the whole description on every call, so repeated calls give the same text
        /// unless the localized title or resource lookups change.
        /// </summary>
        public override void Update()
        {
            // Sidebar color entries are token names kept as plain strings, while every file name,
            // the two .json assets included, goes through GetImageResource.
            JObject uiJson = new JObject
            {
                { "title", Text.PConScreen.Resources.COM_SID_WORKSPACE_CBDEC_WORKSPACE  },
                { "type", "ExtPageLayer" },
                { "focused_icon", ResourcePConScreen.GetImageResource("smartmonitor_home_i_mode_workmode.svg") },
                { "extension", new JObject
                    {
                        { "lighting_url", ResourcePConScreen.GetImageResource("home_i_modelighting_workspace.svg") },
                        { "lighting_url_portrait", ResourcePConScreen.GetImageResource("home_i_modelighting_workspace_vertical.svg") },
                        { "selected_icon", ResourcePConScreen.GetImageResource("smartmonitor_home_i_mode_selected_workmode.svg") },
                        { "loading_icon", ResourcePConScreen.GetImageResource("loading_workmode.json") },
                        { "color_table", ResourcePConScreen.GetImageResource("Workspace_custom_colortable_2022.json")},
                        { "sidebar_fold_colorchip", "CC_Workspace_Side_1" },
                        { "sidebar_spread_colorchip", "CC_Workspace_Side_2" },
                        { "sidebar_system_colorpreset", "CP_Workspace_Icon_1" },
                        { "sidebar_system_color_normal", "CC_Workspace_Icon_100" },
                        { "sidebar_system_color_selected", "CC_Workspace_Icon_70" },
                        { "sidebar_system_color_disabled", "CC_Workspace_Icon_30" },
                        { "app_id", ResourcePConScreen.PACKAGE_ID },
                    }
                },
            };

            // JObject.ToString writes indented JSON; UIJson is overwritten, not merged.
            UIJson = uiJson.ToString();
        }
    }
}
