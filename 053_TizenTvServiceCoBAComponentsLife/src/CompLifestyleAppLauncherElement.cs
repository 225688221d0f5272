/*
 * Element describing the app launcher row. Update serializes a row with priority 5, with the layer
 * type and style set for an app list.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    class CompLifestyleAppLauncherElement : Element
    {
        public CompLifestyleAppLauncherElement(Entity parent, string json = null) : base(parent, json)
        {

        }
        public override void Update()
        {
            UIJsonRow row = new UIJsonRow();
            row.priority = 5;
            row.extension.layer_type = "applist";
            row.extension.layer_style = "applist01";
            UIJson = row.ToString();
        }
    }
}
