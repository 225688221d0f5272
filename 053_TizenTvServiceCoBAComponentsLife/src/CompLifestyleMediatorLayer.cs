/*
 * Middle level of the mediator row: a layer that always holds exactly one mediator tile and
 * renders through the shared CompLifestyleLayerElementBase.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    internal class CompLifestyleMediatorLayer : Component
    {
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompLifestyleMediatorLayer(parent, instanceId);
        }

        public static readonly string CLASS_ID = "d/art.mediator.layer";

        public CompLifestyleMediatorLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, new CompLifestyleMediatorLayerCache(this));
            Elements = new Element[] { new CompLifestyleLayerElementBase(this) };
            // The single element is current, so every update of the layer renders through it.
            CurrentElement = Elements[0];
        }
    }

    internal class CompLifestyleMediatorLayerCache : ComponentCache
    {
        public CompLifestyleMediatorLayerCache(Component component) : base(component)
        {
        }

        public override bool GetItems(out string[] items)
        {
            // The child list is fixed to one tile class ID, so the layer never varies with data;
            // only the tile reads the mediator text.
            items = new string[] { CompLifestyleMediatorTile.CLASS_ID };

            return true;
        }
    }
}
