/*
 * Builds the ButtonPreview UI JSON for one bottom-bar button, choosing its focused icon and label
 * from the owning PrinoRiaBottomItem's instance id.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core.Util;

using Tizen.TV.Service.CoBA.Common;

using Tizen.TV.System;
using Tizen.TV.System.Config;

using Tizen.TV.UIFW.UIConfig;

using Tizen.Tv.App.CoBA.Components.DHCategory;

namespace Tizen.Tv.App.CoBA.Components.WelrolorBottom
{
    public class WelrolorBottomItemElement : Element
    {
        public WelrolorBottomItemElement(Entity parent)
            : base(parent)
        {
        }

        ~WelrolorBottomItemElement()
        {
        }

        /// <summary>
        /// Builds the button's UI JSON from the parent item's instance id; without a
        /// PrinoRiaBottomItem parent, UIJson is left unchanged.
        /// </summary>
        public override void Update()
        {
            PrinoRiaBottomItem item = Parent as PrinoRiaBottomItem;

            if (item == null)
            {
                FSLogger.ErrorC("Parent is null");
                return;
            }

            JObject uiJson = new JObject
            {
                { "type", "ButtonPreview" }
            };

            // Stays empty for an unrecognized instance id, which then gets no focused_icon and an
            // empty btn_text.
            var text = "";
            switch (item.InstanceID)
            {
                case "UP":
                    // Icons come from the other app's resources; on Tizen Lite the arrow uses webp
                    // while the lock uses png, and other builds use svg for both.
                    uiJson.Add("focused_icon", ResourceUtility.GetResourcePath("com.quavilor.tv.csfs", "home_i_icon_arrow_up." + (FSSystemProperty.IsTizenLite ? "webp" : "svg")));
                    text = ResourceDHCategory.Text(ResourceDHCategory.TextType.UT_WELROLOR_HOME_KEY_USER_LIST);
                    break;
                case "LOCK":
                    uiJson.Add("focused_icon", ResourceUtility.GetResourcePath("com.quavilor.tv.csfs", "eden_i_icon_lock." + (FSSystemProperty.IsTizenLite ? "png" : "svg")));
                    text = ResourceDHCategory.Text(ResourceDHCategory.TextType.UT_WELROLOR_HOME_KEY_PROGRAM_LOCK);
                    break;
                default:
                    break;
            }

            // For UP, the result holds type ButtonPreview, the arrow-up icon path, and the
            // localized user list label under extension.btn_text.
            JObject extension = new JObject
            {
                { "btn_text", text }
            };

            uiJson.Add("extension", extension);

            UIJson = uiJson.ToString();
        }
    }
}
