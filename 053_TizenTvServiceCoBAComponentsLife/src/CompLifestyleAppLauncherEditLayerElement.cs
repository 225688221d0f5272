/*
 * Element for the edit layer; each Update builds a new section titled "Edit" and stores its
 * serialized form as the UI JSON.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.Service.CoBA.Common.FSEventManager;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    class CompLifestyleAppLauncherEditLayerElement : Element
    {
        public CompLifestyleAppLauncherEditLayerElement(Entity parent, string json = null) : base(parent, json)
        {

        }
        public override void Update()
        {
            // A fresh section on every call means nothing carries over from an earlier update.
            UIJsonSection section = new UIJsonSection();
            section.title = "Edit";
            UIJson = section.ToString();
        } 
    }
}
