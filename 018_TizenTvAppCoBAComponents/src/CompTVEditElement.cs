/*
 * Builds the UI JSON for the edit component's single element. When ResourcePConScreen.workMode is
 * false, Update composes a JObject with the focused icon, the view type and an extension object,
 * which carries the tooltip text and a title of zero height and type "none". It then stores the
 * string form in UIJson.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Components.PConScreen;

namespace Tizen.Tv.App.CoBA.Components
{
    public class CompTVEditElement : Element
    {
        public CompTVEditElement(Entity parent, string json = null) : base(parent, json)
        {
        }

        /// <summary>
        /// When workMode is true, UIJson is left as it was.
        /// </summary>
        public override void Update()
        {
            if(ResourcePConScreen.workMode == false)
            {
                JObject extUIJson = new JObject();
                extUIJson.Add("focused_icon", ResourcePConScreen.GetImageResource("home_i_icon_app_edit.svg"));
                extUIJson.Add("type", "PConScreenEditView");

                JObject uiJsonExtensionObject = new JObject();
                uiJsonExtensionObject.Add("tooltip_msg", Text.PConScreen.Resources.TV_SID_PCONTV_CBAUG_EDIT_DEVICE);
                uiJsonExtensionObject.Add("title_height", 0);
                uiJsonExtensionObject.Add("title_type", "none");
                extUIJson.Add("extension", uiJsonExtensionObject);
                UIJson = extUIJson.ToString();
            }
        }
    }
}
