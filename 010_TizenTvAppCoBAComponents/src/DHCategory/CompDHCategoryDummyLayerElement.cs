/*
 * Hides its parent entity whenever Update runs and replaces the element's UI JSON with an object
 * whose only property is type "Dummy".
 */
namespace Tizen.Tv.App.CoBA.Components.DHCategory
{
    using Tizen.TV.Service.CoBA.BPI;

    using Newtonsoft.Json.Linq;

    internal class CompDHCategoryDummyLayerElement : Element
    {
        public CompDHCategoryDummyLayerElement(Entity parent, string json = null) : base(parent, json)
        {
        }

        public override void Update()
        {
            Parent.Visible = false;

            JObject obj = new JObject
            {
                { "type", "Dummy" }
            };

            UIJson = obj.ToString();
        }
    }

}
