/*
 * Builds the fixed edit tile for the home row and defines its JSON shape. The icon comes from the
 * home package, as webp on Tizen Lite devices and svg elsewhere, and the localized tooltip text
 * sits in the nested extension. The tile turns itself into JSON through ToString.
 */
using Newtonsoft.Json;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    public sealed class ResourceEdit
    {
        public static UIJsonEdit Data()
        {
            return new UIJsonEdit
            {
                title = "Edit",
                focused_icon = ResourceUtility.GetResourcePath(ResourceHelper.NEW_COBAHOME_PACKAGE_ID, "home_i_icon_app_edit." + (FSSystemProperty.IsTizenLite ? "webp" : "svg")),
                select_loading_time = 0,
                type = "HomeEditView",
                fixed_position = true,
                extension = new UIJsonEditExtension
                {
                    tooltip_msg = ResourceHelper.GetText(ResourceHelper.TextType.ListEdit)
                }
            };
        }
    }

    public class UIJsonEdit : UIJsonTile
    {
        public bool fixed_position { get; set; }
        public string focused_icon { get; set; }

        public UIJsonEditExtension extension { get; set; } = new UIJsonEditExtension();

        /// <summary>
        /// Serializes this object, nested extension included, with Newtonsoft.Json default
        /// settings.
        /// </summary>
        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    public class UIJsonEditExtension
    {
        public string tooltip_msg { get; set; }
    }
}
