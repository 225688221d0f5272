using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting {
    /// <summary>
    /// Setting Layer Element Class.
    /// </summary>
    internal sealed class SettingLayerElement : Element {

        /// <summary>
        /// Constructor of Setting Layer Element Class.
        /// </summary>
        public SettingLayerElement(Tizen.TV.Service.CoBA.BPI.Entity parent) : base(parent) {
        }

        /// <summary>
        /// Update UI of this Element.
        /// </summary>
        public override void Update() {
            UIJson = ResourceSettingLayer.Data();

            // The resource JSON must parse as an object, or JObject.Parse throws.
            JObject jResSettingLayer = JObject.Parse(UIJson);

            JObject jExtension = new JObject();
            // These extension values are added on every update on top of the base layer resource.
            jExtension.Add("dummy_background_colorpreset", "CP_Plane200");
            jExtension.Add("item_height", 28);
            jExtension.Add("item_width", 28);

            // Add throws if the resource JSON already has an "extension" property.
            jResSettingLayer.Add("extension", jExtension);
            UIJson = jResSettingLayer.ToString();
        }
    }
}
