/*
 * Element for the contextual menu layer whose Update sets UIJson to an empty string on every call.
 */
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    public class ComponentContextualMenuLayerElement : Element
    {
        public ComponentContextualMenuLayerElement(Entity parent, string json = null) : base(parent, json)
        {
        }

        public override void Update()
        {
            UIJson = @"";

        }
    }
}
