/*
 * Element for the launcher layer; each Update stores a fresh section titled "Launcher" as its UI
 * JSON.
 */
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    class CompLifestyleAppLauncherLayerElement : Element
    {
        public CompLifestyleAppLauncherLayerElement(Entity parent, string json = null) : base(parent, json)
        {

        }
        public override void Update()
        {
            UIJsonSection section = new UIJsonSection();
            section.title = "Launcher";
            UIJson = section.ToString();
        }
    }
}
