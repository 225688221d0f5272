/*
 * Builds the layer's UI JSON: each Update asks ResourceMultiScreen for BACKGROUND data keyed by
 * the owning entity's instance ID, which is captured once in the constructor.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    public class CompMultiScreenPresetLayerElement : Element
    {
        private string instanceId;

        public CompMultiScreenPresetLayerElement(Entity parent) : base(parent, null)
        {
            instanceId = parent.InstanceID;
        }
        public override void Update()
        {
            base.UIJson = UIData();
        }

        private string UIData()
        {
            var res = new ResourceMultiScreen();
            return res.Data(ResourceMultiScreen.UIType.BACKGROUND, instanceId);
        }
    }
}
