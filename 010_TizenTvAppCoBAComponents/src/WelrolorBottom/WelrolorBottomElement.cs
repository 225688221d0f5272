/*
 * Produces the root component's UI description as a JSON string for the renderer.
 */
using Newtonsoft.Json.Linq;

using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.WelrolorBottom
{
    public class WelrolorBottomElement : Element
    {
        public WelrolorBottomElement(Entity entity)
            : base(entity)
        {
        }

        /// <summary>
        /// The renderer uses type WelrolorBottom with the bottomlist layer type and bottomlist01
        /// style.
        /// </summary>
        public override void Update()
        {
            JObject jObject = new JObject()
            {
                { "type", "WelrolorBottom" }
            };

            JObject ext = new JObject()
            {
                { "layer_type", "bottomlist" },
                { "layer_style", "bottomlist01" }
            };

            // The layer keys sit inside a nested extension object rather than beside type, and no
            // value varies, so every Update yields the same string.
            jObject.Add("extension", ext);

            UIJson = jObject.ToString();
        }
    }
}
