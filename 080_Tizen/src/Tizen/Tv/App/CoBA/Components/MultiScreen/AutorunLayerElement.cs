/*
 * Builds a fixed UI description for a layer element: the constructor serializes a JSON object
 * holding only a group_gap of 2 into UIJson, and Update leaves it unchanged.
 */
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    class AutorunLayerElement : Element
    {
        private string title = null;

        public AutorunLayerElement(Entity parent) : base(parent, null)
        {
            BuildUIJson();
        }

        private void BuildUIJson()
        {
            JObject json = new JObject();
            json.Add("group_gap", 2);

            UIJson = json.ToString();
        }

        public override void Update()
        {

        }
    }
}
