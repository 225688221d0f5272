/*
 * Element for a banner layer. Update takes the ResourceSection data, sets its dummy background
 * color preset and stores the serialized result as UI JSON.
 */
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    class CompLifestyleBannerLayerElement : Element
    {
        public CompLifestyleBannerLayerElement(Entity parent)
            : base(parent, null)
        {
        }
        public override void Update()
        {
            var us = ResourceSection.Data ();
            us.extension.dummy_background_colorpreset = "CP_Plane200";                
            UIJson = us.ToString();
        }
    }
}
