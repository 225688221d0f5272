/*
 * Layer element whose UI JSON is one object holding group_gap set to 2. It is built once in the
 * constructor, and Update leaves it unchanged.
 */
using Json = Newtonsoft.Json;
using Log = Tizen.TV.Service.CoBA.Common.FSLogger;


namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    internal class MMOLayerElement : BPI.Element
    {
        private string title = null;
        public MMOLayerElement(BPI.Entity parent) : base(parent)
        {
            BuildUIJson();
        }

        private void BuildUIJson()
        {
            Newtonsoft.Json.Linq.JObject jobj = new Newtonsoft.Json.Linq.JObject();
            jobj.Add("group_gap", 2);
            UIJson = jobj.ToString();
        }

        public override void Update()
        {
        }
    }
}
