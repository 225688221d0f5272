/*
 * Emits a fixed UI JSON that sets only type ButtonPreviewLayer, with no extension object.
 */
using Newtonsoft.Json.Linq;

using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.WelrolorBottom
{
    public class WelrolorBottomLayerElement : Element
    {
        public WelrolorBottomLayerElement(Entity entity)
            : base(entity)
        {
        }

        public override void Update()
        {
            JObject jObject = new JObject()
            {
                { "type", "ButtonPreviewLayer" }
            };

            // Unlike the item element, nothing here depends on the parent, so the string never
            // changes.
            UIJson = jObject.ToString();
        }
    }
}
