/*
 * Builds a setup layer component with one element, which renders layer UI JSON from ResourceSetup,
 * and a cache that lists exactly one child: the setup preview component with the same instance ID.
 * SetID rebuilds the element array, the current element and the control together, so changing the
 * ID replaces all three.
 */
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.CoBA.Core
{
    class CompSetupLayer : Component
    {
        public new const       string CLASS_ID = "s/setup.layer";

        public CompSetupLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            SetID(InstanceID);
        }

        public override void SetID(string instanceID)
        {
            base.SetID(instanceID);
            this.Elements          = new Element[] { new CompSetupLayerElement(this) };
            this.CurrentElement    = this.Elements[0];
            m_control = new ComponentControl(this, new CompCacheSetupLayer(this));
        }

        new public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSetupLayer(parent, instanceId);
        }
    }

    class CompCacheSetupLayer : ComponentCache
    {
        public CompCacheSetupLayer(Component component) : base(component) {}

        public override bool GetItems(out string[] items)
        {
            // The child ID pairs the preview class ID with this layer's own instance ID, so the
            // preview gets the same setup identifier.
            items = new[] { Component.ComponentID(CompSetupPreview.CLASS_ID, m_component.InstanceID) };
            return true;
        }
    }

    class CompSetupLayerElement : Element
    {
        public CompSetupLayerElement(Entity parent) : base(parent) {}

        public override void Update()
        {
            UIJson = ResourceSetup.GenerateUIJsonLayer();
        }
    }
}
