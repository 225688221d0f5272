/*
 * Element for the banner row. Update serializes a row with an empty title and priority 0, with
 * extension fields filled by Util.SetBannerLayerStyleData.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    class CompLifestyleBannerElement : Element
    {
        public CompLifestyleBannerElement(Entity parent, string json = null) : base(parent, json)
        {

        }
        public override void Update()
        {
            UIJsonRow row = new UIJsonRow();
            row.title = "";
            row.priority = 0;
            Util.SetBannerLayerStyleData(row.extension);
            UIJson = row.ToString();
        }
    }
}
