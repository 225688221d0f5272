/*
 * Element for the dummy layer whose Update sets UIJson to an empty string each time it runs.
 */
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    public class ComponentDummyLayerElement : Element
    {
        public ComponentDummyLayerElement(Entity parent, string json = null) : base(parent, json)
        {
        }

        public override void Update()
        {
            UIJson = @"";

        }
    }
}
