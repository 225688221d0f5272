/*
 * Builds the setting layer element's UI JSON from the layer resource and appends the same
 * extension block as the edit layer element: a plane background preset and 28 by 28 items.
 */
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    sealed class SettingLayerElement : Element
    {
        public SettingLayerElement(Entity parent) : base(parent, null) { }

        public override void Update()
        {
            UIJson = ResourceSettingLayer.Data();
            JObject obj = JObject.Parse(UIJson);
            JObject temp = new JObject();
            temp.Add("dummy_background_colorpreset", "CP_Plane200");
            temp.Add("item_height", 28);
            temp.Add("item_width", 28);
            JObject ext = temp;
            obj.Add("extension", ext);
            UIJson = obj.ToString();
        }
    }
}
