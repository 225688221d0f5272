/*
 * Builds a JSON UI description on each Update while the screen resource is in work mode, holding a
 * focused icon, view type, divider flag and nested tooltip, and stores it in UIJson.
 */
using Tizen.Tv.App.CoBA.Components.PConScreen;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components
{
    public class CompEditElement : Element
    {
        public CompEditElement(Entity parent, string json = null)
            : base(parent, json)
        {
        }

        public override void Update()
        {
            // When work mode is off, UIJson keeps whatever value it already held.
            if (ResourcePConScreen.workMode == true)
            {
                JObject Data_Intaglio = new JObject();
                Data_Intaglio.Add("focused_icon", ResourcePConScreen.GetImageResource("home_i_icon_app_edit.svg"));
                Data_Intaglio.Add("type", "PConScreenEditView");
                // Stored as a string, "true" when CheckConnHistory reports false.
                Data_Intaglio.Add("group_divider", DeviceListUtil.CheckConnHistory() ? "false" : "true");

                JObject mExtension = new JObject();
                mExtension.Add("tooltip_msg", Text.PConScreen.Resources.TV_SID_PCONTV_CBAUG_EDIT_DEVICE);
                Data_Intaglio.Add("extension", mExtension);

                this.UIJson = Data_Intaglio.ToString();
             FSLogger.Debug("[dbg] CompEditLayer"+this.UIJson);
            }
        }
    }
}
