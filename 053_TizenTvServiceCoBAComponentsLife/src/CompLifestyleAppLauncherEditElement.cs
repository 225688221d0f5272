/*
 * Element for the edit entry; each Update replaces its UI JSON with the serialized ResourceEdit
 * data.
 */
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    class CompLifestyleAppLauncherEditElement : Element
    {
        public CompLifestyleAppLauncherEditElement(Entity parent, string json = null) : base(parent, json)
        {

        }
        public override void Update()
        {
            UIJson = ResourceEdit.Data().ToString();
        }
    }
}
