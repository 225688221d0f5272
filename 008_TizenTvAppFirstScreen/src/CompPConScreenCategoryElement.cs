/*
 * Builds a category element's UI description as JSON: a title plus a layer type, with the type and
 * an extra styling block chosen by ResourcePConScreen.workMode. Update stores the result in
 * UIJson, replacing any earlier value.
 */
using System;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Components.PConScreen;

namespace Tizen.Tv.App.FirstScreen
{
    public class CompPConScreenCategoryElement : Element
    {
        public CompPConScreenCategoryElement(Entity parent, String json = null) : base(parent, json)
        {
        }

        public override void Update()
        {
            JObject extensions = new JObject
            {
                {"title", ResourcePConScreen.GetAppTitle()},
                {"type", "MultiMediaLayer"}
            };

            // Exactly one of these two branches runs: outside work mode only the type changes, and
            // no extension block is added.
            if (!ResourcePConScreen.workMode)
            {
                FSLogger.Info("Update type to PConScreenMultiMediaLayer");
                extensions["type"] = "PConScreenMultiMediaLayer";
            }

            if (ResourcePConScreen.workMode)
            {
                JObject extension = new JObject
                {
                    {"lighting_url", ResourcePConScreen.GetImageResource("home_i_modelighting_workspace.svg")},
                    {"lighting_url_portrait", ResourcePConScreen.GetImageResource("home_i_modelighting_workspace_vertical.svg")},
                    {"bg_colorchip", "CC_Workspace_BG_1"},
                    {"bg_bottom_colorchip", "CC_Workspace_BG_1"},
                    {"menu_colorchip", "CC_Home_Option"}
                };

                // In work mode the type stays MultiMediaLayer and gains landscape and portrait
                // lighting images plus colour chip names under "extension".
                extensions.Add("extension", extension);
            }
            UIJson = extensions.ToString();
        }
    }

}
