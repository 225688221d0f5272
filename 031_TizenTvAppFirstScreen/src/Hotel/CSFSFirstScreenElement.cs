/*
 * Each Update builds one constant JSON object with title, type and hide_priority fields, then
 * stores its serialized text in the inherited UIJson property.
 */
using Tizen.TV.Service.CoBA.BPI;
using Newtonsoft.Json.Linq;

namespace Tizen.Tv.App.FirstScreen.Hotel
{
    public class CSFSFirstScreenElement : Element
    {
        public CSFSFirstScreenElement(Entity parent, string json = null) : base(parent, json)
        {
        }

        public override void Update()
        {
            JObject pJson = new JObject
            {
                {"title", "Smart Hub"},
                {"type", "Config"},
                {"hide_priority", "window"}
            };

            // Assignment replaces whatever UIJson held before, so every call leaves the same text.
            base.UIJson = pJson.ToString();
        }
    }
}
